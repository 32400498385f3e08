/*
 * Removes a fleet only when nothing refers to it. The fleet is restored, a query sent over the bus
 * sums the references to it, and only a zero total lets the removal run inside a unit of work. A
 * missing fleet and existing references each come back as their own event instead of an exception.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Frotas
{
    internal sealed class CasoUsoDescadastrarFrota : CommandHandler<DescadastrarFrota>
    {
        #region Dependencies

        private readonly Bus bus;
        private readonly RepositorioFrota repositorioFrota;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        #endregion

        public CasoUsoDescadastrarFrota(Bus bus,
                                             RepositorioFrota repositorioFrota,
                                             UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioFrota = repositorioFrota;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarFrota request, CancellationToken cancellationToken)
        {
            IdentidadeFrota identidade = new IdentidadeFrota(request.Identidade);

            var frota = await repositorioFrota.Restaurar(identidade, cancellationToken).NoSync();

            if (frota is null)
                return Resultado.Evento(new FrotaNaoEncontrada(request.Identidade));

            var referenciasFrota = await CalcularReferenciasFrota(identidade, cancellationToken).NoSync();

            // Any positive total blocks removal. For example, a total of 3 returns the refusal
            // event and writes nothing, while a total of 0 goes on to delete.
            if (referenciasFrota.Total > 0)
            {
                return Resultado.Evento(new NaoPermitidoDescadastrarFrotaComSubordinados(identidade.Valor));
            }

            // The removal is given the aggregate restored above, not just its identity.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioFrota.Remover(frota, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new FrotaDescadastrada(request.Identidade));
        }

        /// <summary>
        /// Sends the sum query keyed by the identity's raw value and returns the bus task directly,
        /// so the caller is the one that awaits the result.
        /// </summary>
        private Task<SomaReferenciasFrota> CalcularReferenciasFrota(IdentidadeFrota identidade,
                                                                    CancellationToken cancellationToken)
        {
            return bus.Send(new ObterSomaReferenciasFrota(identidade.Valor), cancellationToken);
        }
    }
}
