/*
 * Deletes a service order by its identity, provided it exists and nothing refers to it. The
 * handler restores the order and obtains a reference count through the bus. It removes the order
 * inside a unit of work only when that count is not above zero; otherwise it returns a failure
 * event and changes nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoOrdemServico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.OrdensServico
{
    internal sealed class CasoUsoDescadastrarOrdemServico :
        CommandHandler<DescadastrarOrdemServico>
    {
        private readonly Bus bus;
        private readonly RepositorioOrdemServico repositorioOrdemServico;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoDescadastrarOrdemServico(Bus bus, RepositorioOrdemServico repositorioOrdemServico, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioOrdemServico = repositorioOrdemServico;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarOrdemServico request, CancellationToken cancellationToken)
        {
            IdentidadeOrdemServico identidade = new(request.Identidade);
            // The restored aggregate is what Remover receives; a null result ends the command with
            // OrdemServicoNaoEncontrada.
            OrdemServico? ordemServico = await repositorioOrdemServico.Restaurar(identidade, cancellationToken).NoSync();
            if (ordemServico is null)
                return Resultado.Evento(new OrdemServicoNaoEncontrada(request.Identidade));
            SomaReferenciasOrdemServico referenciasOrdemServico = await CalcularReferenciasOrdemServico(identidade, cancellationToken).NoSync();
            // Any positive total blocks removal; for example, a total of 3 returns
            // NaoPermitidoDescadastrarOrdemServicoComSubordinados.
            if (referenciasOrdemServico.Total > 0)
                return Resultado.Evento(new NaoPermitidoDescadastrarOrdemServicoComSubordinados(identidade.Valor));
            // The unit is begun before Remover uses its Context and is committed afterward.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioOrdemServico.Remover(ordemServico, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            return Resultado.Evento(new OrdemServicoDescadastrada(request.Identidade));
        }
        /// <summary>
        /// The count is the answer to ObterSomaReferenciasOrdemServico sent over the bus with the
        /// raw identity value.
        /// </summary>
        private Task<SomaReferenciasOrdemServico> CalcularReferenciasOrdemServico(IdentidadeOrdemServico identidade, CancellationToken cancellationToken)
            => bus.Send(new ObterSomaReferenciasOrdemServico(identidade.Valor), cancellationToken);
    }
}
