/*
 * Removes a ReceitaContratoOperacional identified by a receita and an operational contract built
 * from a service order and an operation. The aggregate is restored first, and a not-found event
 * carrying the three request ids is returned when it is absent. Otherwise it is removed inside a
 * unit of work. A descadastrada event is then returned with the aggregate's dosage, product total
 * and controller number.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoReceitaContratoOperacional;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ReceitasContratoOperacional
{
    internal sealed class CasoUsoDescadastrarReceitaContratoOperacional : CommandHandler<DescadastrarReceitaContratoOperacional>
    {
        private readonly Bus bus;
        private readonly RepositorioReceitaContratoOperacional repositorioReceitaContratoOperacional;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarReceitaContratoOperacional
            (Bus bus,
            RepositorioReceitaContratoOperacional repositorioReceitaContratoOperacional,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioReceitaContratoOperacional = repositorioReceitaContratoOperacional;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            DescadastrarReceitaContratoOperacional request,
            CancellationToken cancellationToken)
        {
            // The identity is built the same way as at creation: the receita plus the
            // IdentidadeOrdemServico and IdentidadeOperacao pair.
            var identidadeContratoOperacional =
                new IdentidadeContratoOperacional(
                    new IdentidadeOrdemServico(request.IdentidadeOrdemServico),
                    new IdentidadeOperacao(request.IdentidadeOperacao));

            var identidadeReceita = new IdentidadeReceita(request.IdentidadeReceita);

            // Restoring first both confirms the record exists and loads the values the event needs
            // after removal.
            var receitaContratoOperacional =
                await repositorioReceitaContratoOperacional.Restaurar(
                    new IdentidadeReceitaContratoOperacional(identidadeReceita, identidadeContratoOperacional), cancellationToken).NoSync();

            if (receitaContratoOperacional == null)
            {
                return Resultado.Evento(
                    new ReceitaContratoOperacionalNaoEncontrada(
                        request.IdentidadeReceita,
                        request.IdentidadeOrdemServico,
                        request.IdentidadeOperacao));
            }

            // Remover runs inside the unit of work opened by Begin; if it throws, Commit is not
            // reached and no event is returned.
            using (var unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioReceitaContratoOperacional.Remover(receitaContratoOperacional, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The removed aggregate is still held in memory, so its values are read here after the
            // commit; unset optional fields come back as null through ?..
            return Resultado.Evento(new ReceitaContratoOperacionalDescadastrada(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, receitaContratoOperacional.Dosagem?.Valor, receitaContratoOperacional.TotalProduto?.Valor, receitaContratoOperacional.NumeroControlador?.Valor));
        }
    }
}
