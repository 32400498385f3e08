/*
 * Removes a person after confirming that the person exists and that nothing else references them.
 * The reference count comes from a query sent through the bus, and the removal itself runs in a
 * unit of work. Each outcome (missing person, remaining references or success) is reported as a
 * single event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Resultado = Solribex.Dominio.Aplicacao.Resultado;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas
{
    internal sealed class CasoUsoDescadastrarPessoa :
        CommandHandler<DescadastrarPessoa>
    {
        private readonly Bus bus;
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarPessoa(
            Bus bus,
            RepositorioPessoa repositorioPessoa,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            DescadastrarPessoa request,
            CancellationToken cancellationToken)
        {
            var identidade = new IdentidadePessoa(request.Identidade);
            // The restored aggregate is kept because Remover takes the Pessoa itself, not just the
            // identity.
            var pessoa = await repositorioPessoa.Restaurar(identidade, cancellationToken).NoSync();

            if (pessoa == null)
                return Resultado.Evento(new PessoaNaoEncontrada(request.Identidade));

            var referenciasPessoa = await CalcularReferenciasPessoa(identidade, cancellationToken).NoSync();

            // Any positive total blocks removal; for example, a total of 1 returns
            // NaoPermitidoDescadastrarPessoaComSubordinados, and the repository is not written to.
            if (referenciasPessoa.Total > 0)
            {
                return Resultado.Evento(new NaoPermitidoDescadastrarPessoaComSubordinados(identidade.Valor));
            }

            // Commit runs only if Remover completes; an exception skips it, and the using still
            // disposes the unit of work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioPessoa.Remover(pessoa, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new PessoaDescadastrada(request.Identidade));
        }

        /// <summary>
        /// Returns the bus task directly instead of awaiting it, so the caller's await receives the
        /// SomaReferenciasPessoa result.
        /// </summary>
        private Task<SomaReferenciasPessoa> CalcularReferenciasPessoa(IdentidadePessoa identidade, CancellationToken cancellationToken)
        {
            return bus.Send(
                new ObterSomaReferenciasPessoa(identidade.Valor),
                cancellationToken);
        }
    }
}
